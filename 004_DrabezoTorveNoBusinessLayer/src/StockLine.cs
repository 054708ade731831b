/*
 * Wraps one stock row, keyed by item and owner, that holds the stock value, minimum stock and
 * costs of an item for a club. Properties map database nulls to C# nulls, except Cost, which gives
 * zero. Setting StockValue or MinimumStock changes only the row. Update writes those two values
 * straight to the database and inserts a row for the item and owner when none exists yet.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class StockLine : BusinessObject, IEntity
    {
        private readonly STSTOCKRow mRow;

        public int ItemId => mRow.item_id;
        public int OwnerId => mRow.owner;

        /// <summary>
        /// The entity id is the item id, so lines of the same item under different owners share an
        /// id.
        /// </summary>
        int IEntity.Id => ItemId;

        /// <summary>The item's name; it is not changed through a stock line.</summary>
        public string Description { get => PosItemName; set { } }

        /// <summary>Saves stock and minimum stock, creating the stock row of this item and club when there is none.</summary>
        public ReturnModel Update(string aEmployee = "")
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // A null count counts as none, so the row is inserted rather than updated.
                if ((DataLayer.DLStock.CountExists(lConnection, ItemId, OwnerId) ?? 0) == 0)
                    DataLayer.DLStock.InsertStock(lConnection, ItemId, OwnerId, StockValue, Now, MinimumStock);
                else
                    DataLayer.DLStock.UpdateStock2(lConnection, StockValue, Now, MinimumStock, ItemId, OwnerId);
            }
            // A fresh ReturnModel comes back whether or not the insert or update changed any rows.
            return new ReturnModel();
        }

        /// <summary>Stock lines are not deleted, as in StockLines.Delete.</summary>
        public bool Delete(string aEmployee = "")
        {
            return false;
        }

        /// <summary>
        /// Without a connected user, Club returns null.
        /// </summary>
        public StockLine(STSTOCKRow aRow)
        {
            mRow = aRow;
        }

        public StockLine(STSTOCKRow aRow, ConnectedUser aConnectedUser)
        {
            mRow = aRow;
            ConnectedUser = aConnectedUser;
        }

        public string PosItemName
        {
            get
            {
                if (!mRow.Ispos_nameNull())
                {
                    return mRow.pos_name;
                }
                return "";
            }
        }

        public Club Club => ConnectedUser?.Clubs.FindByClubId(mRow.owner);
        
        /// <summary>
        /// Reads the same column as MinimumStock, but has no setter.
        /// </summary>
        public int? MinStock
        {
            get
            {
                if (mRow.Ismin_stockNull()) return null;
                return mRow.min_stock;
            }
        }

        public int? StockValue
        {
            get
            {
                if (mRow.Isstock_valueNull()) return null;
                return mRow.stock_value;
            }
            set
            {
                if (value.HasValue)
                {
                    mRow.stock_value = value.Value;
                }
                else
                {
                    mRow.Setstock_valueNull();
                }
            }
        }
        
        public int? MinimumStock
        {
            get
            {
                if (mRow.Ismin_stockNull()) return null;

                return mRow.min_stock;
            }
            set
            {
                if (value.HasValue)
                {
                    mRow.min_stock = value.Value;
                }
                else
                {
                    mRow.Setmin_stockNull();
                }
            }
        }

        public decimal? PurchaseCost
        {
            get
            {
                if (mRow.Ispurchase_costNull()) return null;
                return mRow.purchase_cost;
            }
        }

        public decimal Cost
        {
            get
            {
                // A null cost reads as zero, unlike PurchaseCost, which stays null.
                if (mRow.IscostNull()) return decimal.Zero;
                return mRow.cost;
            }
        }
    }
}
