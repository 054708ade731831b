/*
 * Wraps one sales order origin row and exposes its name, colour and its active, default and online
 * flags. The setters change only the held row until Update writes that row through the origin
 * table adapter. Delete removes the origin from the database by id.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderOrigin:BusinessObject, IEntity
    {
        private readonly DLPos.STSALESORDERORIGINRow mData;

        public int Id => mData.origin_id;

        public bool IsInUse => false;

        public SalesOrderOrigin(ConnectedUser aConnectedUser, DLPos.STSALESORDERORIGINRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public string Description
        {
            get => mData.origin_name;
            set => mData.origin_name = value;
        }


        public int Color
        {
            // A null colour reads as 0, which SalesOrderOrigins.GetColor treats as no colour and
            // replaces with grey.
            get => mData.IscolorNull() ? 0 : mData.color;
            set => mData.color = value;
        }

        public bool Active
        {
            get => mData.active;
            set => mData.active = value;
        }

        public bool IsDefault
        {
            get => mData.is_default;
            set => mData.is_default = value;
        }

        public bool IsOnline
        {
            get => mData.is_online;
            set => mData.is_online = value;
        }

        public ReturnModel Update(string aEmployee="")
        {
            using (STSALESORDERORIGINTableAdapter adapter = this.TableAdapters.SalesOrderOriginTableAdapter)
            {
                // The adapter writes this single row according to its row state: added, modified
                // or deleted.
                adapter.Update(mData);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee="")
        {
            // IsInUse returns false, so this guard lets the delete through.
            if (IsInUse) return false;

            using (STSALESORDERORIGINTableAdapter adapter = this.TableAdapters.SalesOrderOriginTableAdapter)
            {
                adapter.Delete(Id);
                return true;
            }
        }
    }
}
