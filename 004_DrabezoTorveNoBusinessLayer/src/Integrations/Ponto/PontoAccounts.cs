/*
 * Loads one organisation's Ponto account rows into a typed table and exposes each row that is not
 * deleted as a PontoAccount sharing that row. Add and Delete change the database through a table
 * adapter and then rebuild the item list from the table.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
    public class PontoAccounts : BaseEnumerable<PontoAccount>
    {
        readonly STPONTOACCOUNTDataTable _Pontos;

        public STPONTOACCOUNTDataTable Getdata
        {
            get
            {
                return _Pontos;
            }
        }

        public PontoAccounts(ConnectedUser aConnectedUser, string organisationId) : base(aConnectedUser)
        {
            _Pontos = new STPONTOACCOUNTDataTable();
            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                objTA.FillByOrgId(_Pontos, organisationId);
                this.ResetList();
            }
        }

        /// <summary>
        /// Rebuilds Items under the base class lock, skipping rows whose state is Deleted, so a
        /// reader never sees a half-built list through that lock.
        /// </summary>
        void ResetList()
        {
            lock (this.Lock)
            {
                this.Items.Clear();
                foreach (STPONTOACCOUNTRow objDR in _Pontos.Rows)
                    if (objDR.RowState != System.Data.DataRowState.Deleted)
                        this.Items.Add(new PontoAccount(this.ConnectedUser, objDR));
            }
        }

        /// <summary>
        /// The pair must be in the loaded table: otherwise FindByorg_idaccount_id gives null and
        /// the Delete call throws before the database is touched. AcceptChanges removes the deleted
        /// row from the table, so the rebuilt list no longer holds it.
        /// </summary>
        public void Delete(string organisationId, string accountId)
        {
            STPONTOACCOUNTRow objDR = Getdata.FindByorg_idaccount_id(organisationId, accountId);
            objDR.Delete();
            _Pontos.AcceptChanges();

            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                objTA.Delete(organisationId, accountId);
                this.ResetList();
            }
        }

        /// <summary>
        /// New rows start with status "new", the current time as creation date, and an empty marker
        /// and sync timestamp. The name is cut to 100 characters, and a null name becomes an empty
        /// string. A null expiry date stores no expiry.
        /// </summary>
        public void Add(string aName, 
            string organisationId,
            string accountId, 
            string iban,
            string aRecipients,
            int aType,
            int OwnerId, 
            DateTime? expirationDate)
        {
            aName = BusinessObject.Truncate(aName == null ? "" : aName, 100);
            
            using (STPONTOACCOUNTTableAdapter objTA = new STPONTOACCOUNTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                objTA.Insert(organisationId,
                    accountId,
                    aName,
                    "new",
                    aRecipients,
                    "",
                    "",
                    Now,
                    null,
                    aType,
                    OwnerId,
                    expirationDate,
                    iban,
                    null);

                // Refills the table for the organisationId passed in, so the new row shows up in
                // the rebuilt list.
                objTA.FillByOrgId(_Pontos, organisationId);
                this.ResetList();
            }
        }

        /// <summary>
        /// Linear scan over the current items by AccountId; returns null when no item matches.
        /// </summary>
        public PontoAccount FindById(string accountId)
        {
            foreach (var acc in this)
                if (acc.AccountId == accountId)
                    return acc;
            return null;
        }
    }
}
