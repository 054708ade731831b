/*
 * Wraps stored QR code rows and creates new ones. QrCode holds a single STQRCODE row, loaded by id
 * or by QR string, and exposes its columns, returning null for empty date columns. It also records
 * when a single-use code is consumed. QrCodeFactory.Add inserts a row whose QR string is a fresh
 * GUID, reads back the latest id for the same type and item, and returns it as a QrCode.
 * ConnectedUser supplies the database connections, the POS item list and error reporting.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Dynamic;
using System.Linq;
using static Drabezo.TorveNo.BusinessLayer.QrCode;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class QrCode : BusinessObject
    {
        /// <summary>
        /// Every property reads from this row, and SetUsed changes it in memory as well as in the
        /// database.
        /// </summary>
        private readonly STQRCODERow mRow;

        public enum QrTypes
        {
            Member = 1,
            Employee = 2,
            CheckIn = 3
        }

        public int ItemId
        {
            get { return mRow.item_id; }
        }
        public int Id
        {
            get { return mRow.qr_id; }
        }

        public string QrString
        {
            get { return mRow.qr_string; }
        }

        public bool SingleUse
        {
            get { return mRow.single_use; }
        }

        public DateTime? ValidFrom
        {
            get { return mRow.Isvalid_fromNull() ? null : mRow.valid_from; }
        }

        public DateTime? ValidTo
        {
            get { return mRow.Isvalid_toNull() ? null : mRow.valid_to; }
        }

        /// <summary>
        /// False when positem_id is null, and also when the id is not in ConnectedUser.PosItems.
        /// </summary>
        public bool HasPosItem
        {
            get { return mRow.Ispositem_idNull() ? false : ConnectedUser.PosItems.Contains(mRow.positem_id); }
        }

        public PosItem PosItem
        {
            get { return ConnectedUser.PosItems.FindById(mRow.positem_id); }
        }

        /// <summary>
        /// The cast does not check the value, so a stored number outside 1–3 gives an unnamed enum
        /// value rather than an error.
        /// </summary>
        public QrTypes QrType
        {
            get { return (QrTypes)mRow.qr_type; }
        }

        public DateTime CreatedOn
        {
            get { return mRow.created_on; }
        }

        public string CreatedBy
        {
            get { return mRow.created_by; }
        }
        public DateTime? UsedOn
        {
            get { return mRow.Isused_onNull() ? null : mRow.used_on; }
        }

        public QrCode(ConnectedUser aConnectedUser, STQRCODERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Throws BLException(QrIdNotFound) when no row matches; if several match, only the first
        /// is kept.
        /// </summary>
        public QrCode(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (STQRCODETableAdapter lTable = TableAdapters.Create<STQRCODETableAdapter>())
            {
                STQRCODEDataTable lRows = lTable.GetDataByQrId(aId);
                if (lRows.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.QrIdNotFound);
                }
                mRow = lRows[0];
            }
        }

        /// <summary>
        /// A missing string is reported with the same QrIdNotFound code as a missing id.
        /// </summary>
        public QrCode(ConnectedUser aConnectedUser, string aQrString)
        {
            ConnectedUser = aConnectedUser;
            using (STQRCODETableAdapter lTable = TableAdapters.Create<STQRCODETableAdapter>())
            {
                STQRCODEDataTable lRows = lTable.GetDataByQrString(aQrString);
                if (lRows.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.QrIdNotFound);
                }
                mRow = lRows[0];
            }
        }

        /// <summary>
        /// Codes that are not single-use never count as already used, even when UsedOn is set.
        /// </summary>
        public bool IsAlreadyUsed
        {
            get { return UsedOn != null && SingleUse; }
        }
        
        /// <summary>
        /// Stamps used_on on the in-memory row and writes the time through DLQrCodes.UpdateUsedOn,
        /// so Update is not needed afterwards.
        /// </summary>
        public void SetUsed()
        {
            mRow.used_on = this.Now;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {

                DataLayer.DLQrCodes.UpdateUsedOn(lConnection, Now, this.Id);
            }
        }
        /// <summary>
        /// Returns an empty string unless IsAlreadyUsed. The shown time gets shorter the closer it
        /// is to now: a use earlier today shows as "14:05", one this year as "03/07 14:05", and an
        /// older one as "03/07/2023 14:05".
        /// </summary>
        public string AlreadyUsedMessage(string aLanguageId, string aFullName)
        {
            if (!IsAlreadyUsed) { return string.Empty; }

            string lUsedOn;
            if (UsedOn.Value.Date == Now.Date)
            {
                lUsedOn = UsedOn.Value.ToString("H:mm");
            }
            else if (UsedOn.Value.Year == Now.Year)
            {
                lUsedOn = UsedOn.Value.ToString("dd/MM H:mm");
            }
            else
            {
                lUsedOn = UsedOn.Value.ToString("dd/MM/yyyy H:mm");
            }

            return Translate("msgQRcodeAlreadyUsed", aLanguageId, aFullName, lUsedOn, "", "");
        }

        /// <summary>
        /// Writes the row's pending changes back through the table adapter.
        /// </summary>
        public void Update()
        {
            using (STQRCODETableAdapter lTable = TableAdapters.Create<STQRCODETableAdapter>())
            {
                lTable.Update(mRow);
            }
        }
    }


    public class QrCodeFactory : BusinessObject
    {

        public QrCodeFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Codes without a POS item replace earlier codes of the same type and item, because those
        /// are deleted first. Codes with a POS item are added alongside existing ones.
        /// </summary>
        public QrCode Add(QrTypes aQrType, int aItemId, string aCreatedBy, bool aSingleUse = true, 
            DateTime? ValidFrom = null, DateTime? ValidTo = null, int? aPosItemId = null)
        {
            // Records the step last reached: 1 opening the adapter, 2 inserting, 3 reading back, 4
            // loading, 5 waiting, 9 giving up.
            int lDebugCode = 0;
            try
            {
                lDebugCode = 1;
                using (STQRCODETableAdapter lTable = TableAdapters.Create<STQRCODETableAdapter>())
                {
                    // If not using pos items (Old qr codes pos_item_id is null) delete existing QR codes
                    if (aPosItemId == null)
                    {
                        using (SqlConnection lConnection = ConnectedUser.GetConnection())
                        {
                            DataLayer.DLQrCodes.DeleteQRCode(lConnection, (int)aQrType, aItemId);
                        }
                    }

                    // Up to three attempts. Each attempt inserts another row, so an attempt whose
                    // read-back fails leaves its row in the table.
                    for (int i = 0; i < 3; i++)
                    {
                        lDebugCode = 2;
                        lTable.Insert(Guid.NewGuid().ToString(), (int)aQrType, aItemId, ValidFrom, ValidTo, this.Now, aCreatedBy, aSingleUse, null, aPosItemId);

                        //Fetch latest Qr code (Either the one just inserted or a newer one, in which case db is fucked up )
                        lDebugCode = 3;
                        int? lId;

                        using (SqlConnection lConnection = ConnectedUser.GetConnection())
                        {
                            // Returns the highest id for this type and item, which may belong to a
                            // row other than the one just inserted.
                            lId = (int?)DataLayer.DLQrCodes.SelectLastId(lConnection, (int)aQrType, aItemId);
                        }
                        if (lId != null)
                        {
                            try
                            {
                                lDebugCode = 4;
                                // If the id cannot be loaded, the BLException is swallowed and the
                                // loop waits 200 ms before trying again.
                                return new QrCode(ConnectedUser, lId.Value);
                            }
                            catch (BLException)
                            {
                            }
                        }
                        lDebugCode = 5;
                        System.Threading.Thread.Sleep(200);
                    }

                    lDebugCode = 9;
                    // Reached only after all three attempts failed to load a row.
                    throw new BLException(ReturnCodes.QrIdNotFound);
                }
            }
            catch (Exception lException)
            {
                // The message carries the step code and the inputs. `throw;` then rethrows the
                // original exception with its stack.
                string lExceptionText = lException.Message + $" | DebugCode: {lDebugCode} aQrType: {aQrType} aItemId: {aItemId} aCreatedBy: {aCreatedBy}";
                ConnectedUser.SendClubError(lExceptionText);
                throw;
            }

        }


    }
}
