/*
 * Wraps one sales order status row and exposes its name, document title, colour and the boolean
 * columns active, initial, is_readonly, send_email and create_invoice. The setters change only the
 * held row until Update writes that row through the status table adapter. Delete removes the
 * status from the database by id.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderStatus:BusinessObject, IEntity
    {
        private readonly DLPos.STSALESORDERSTATUSRow mData;

        public int Id => mData.status_id;

        public bool IsInUse => false;

        public SalesOrderStatus(ConnectedUser aConnectedUser, DLPos.STSALESORDERSTATUSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public string Description
        {
            get => mData.status_name;
            set => mData.status_name = value;
        }

        public string DocumentTitle
        {
            // A null document title reads as an empty string; the plain boolean getters assume
            // their columns are never null.
            get => mData.Isdocument_titleNull() ? string.Empty : mData.document_title;
            set => mData.document_title = value;
        }

        public bool Active
        {
            get => mData.active;
            set => mData.active = value;
        }

        public bool IsInitial
        {
            get => mData.initial;
            set => mData.initial = value;
        }
        public bool IsReadyOnly
        {
            get => mData.is_readonly;
            set => mData.is_readonly = value;
        }
        public bool SendEmail
        {
            get => mData.send_email;
            set => mData.send_email = value;
        }

        public bool CreateIvoice
        {
            get => mData.create_invoice;
            set => mData.create_invoice = value;
        }


        public int Color
        {
            // A null colour reads as 0.
            get => mData.IscolorNull() ? 0 : mData.color;
            set => mData.color = value;
        }

        public ReturnModel Update(string aEmployee="")
        {
            using (STSALESORDERSTATUSTableAdapter adapter = this.TableAdapters.SalesOrderStatusTableAdapter)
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

            using (STSALESORDERSTATUSTableAdapter adapter = this.TableAdapters.SalesOrderStatusTableAdapter)
            {
                adapter.Delete(Id);
                return true;
            }
        }
    }
}
