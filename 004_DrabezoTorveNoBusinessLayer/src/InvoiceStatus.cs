/*
 * Wraps one STINVOICESTATUS row, with properties reading and writing the row and Update saving it
 * through the adapter. The auto_codabox column is read and written by name only when the table has
 * it; then Update also calls DLInvoiceAutoSend.SetStatusCodabox with the value read before the
 * save and calls ConnectedUser.RefreshMyTorveNo with INVOICESTATUS. Delete first moves invoices in
 * this status to status 0, then deletes the status row.
 */
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a status of an invoice in the database.
    /// </summary>
    public class InvoiceStatus : BusinessObject, IEntity
    {
        #region == Fields ==

        /// <summary>
        /// Contains underlying data
        /// </summary>
        private readonly STINVOICESTATUSRow _data;
        #endregion


        public int Id
        {
            get { return _data.status_id; }
        }


        public bool IsInUse
        {
            // Always false, so Delete always goes ahead.
            get { return false;}
        }
        
        public InvoiceStatus(ConnectedUser aConnectedUser, STINVOICESTATUSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _data = aRow;
        }

        public string Description
        {
            get { return this._data.Isstatus_nameNull() ? "" : this._data.status_name; }
            set
            {
                this._data.status_name = value;
            }
        }

        public bool Active
        {
            get { return this._data.active; }
            set { _data.active = value; }
        }
        public bool AutoSend
        {
            get { return this._data.auto_send; }
            set { _data.auto_send = value; }
        }
        public bool AutoCodabox
        {
            // Gives false when the column is missing, NULL or not a bool.
            get { return _data.Table.Columns.Contains("auto_codabox") && _data["auto_codabox"] is bool && (bool)_data["auto_codabox"]; }
            // The value is ignored when the table has no auto_codabox column.
            set { if (_data.Table.Columns.Contains("auto_codabox")) _data["auto_codabox"] = value; }
        }
        public bool IsInitial
        {
            get { return this._data.initial; }
            set { _data.initial = value; }
        }

        public int? NextStatusId
        {
            // A NULL next_status_id maps to null, and assigning null writes NULL back through
            // Setnext_status_idNull.
            get { return _data.Isnext_status_idNull() ? null : new int?(_data.next_status_id); }
            set {
                if (value.HasValue)
                    _data.next_status_id = value.Value;
                else
                    _data.Setnext_status_idNull();
            }
        }

        public int ReadOnlyDays
        {
            get { return _data.readonly_days; }
            set { _data.readonly_days = value; }
        }

        public int Color
        {
            get { return this._data.IscolorNull() ? 0 : _data.color; }
            set { this._data.color = value; }
        }

        /// <summary>
        /// Updates the underlying data.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            // The flag is read before the save, and that value is what SetStatusCodabox receives.
            var prevAuto = AutoCodabox;

            using (STINVOICESTATUSTableAdapter ada = TableAdapters.InvoiceStatusTableAdapter)
            {
                ada.Update(_data);
                if (_data.Table.Columns.Contains("auto_codabox"))
                {
                    // An error in the follow-up call is logged and not rethrown, so the saved row
                    // stands and Update still returns a default ReturnModel.
                    try
                    {
                        using (var conn = ConnectedUser.GetConnection())
                            DLInvoiceAutoSend.SetStatusCodabox(conn, Id, prevAuto);
                    }
                    catch (Exception e) { ConnectedUser.InsertLoggingError(e, "InvoiceStatus.Update auto_codabox"); }
                    ConnectedUser.RefreshMyTorveNo("INVOICESTATUS");
                }
                return new ReturnModel(); 
            }
        }

        public bool Delete(string aEmployee = "")
        {
            if (!IsInUse)
            {
                // Moves every invoice in this status to status 0 before deleting, so no invoice
                // keeps the removed id.
                ConnectedUser.ExecuteSQL("UPDATE POS.STINVOICE SET STATUS = 0 WHERE STATUS = " + this.Id, true);

                using (STINVOICESTATUSTableAdapter ada = TableAdapters.InvoiceStatusTableAdapter)
                {
                    ada.Delete(Id);
                    return true;
                }
            }

            return false;
        }
    }
}
