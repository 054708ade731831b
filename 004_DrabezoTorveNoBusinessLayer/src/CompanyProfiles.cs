using System;
using System.Data;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    ///<summary>
    /// Represents the STCOMPANYPROFILE table. For holding legal info for an invoice (both client and supplier info)
    ///</summary>
    public class CompanyProfiles : BaseEntities<CompanyProfile>
    {
        protected override string TitleKey => "lblcompanyprofiles";

        protected override string SubtitleKey => "lblFinancialInfoDsecription";

        private Drabezo.TorveNo.DataLayer.DLGeneral.STCOMPANYPROFILEDataTable _data;

        public CompanyProfiles(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// The table is shared with the caller, not copied, so changes made here show up in the
        /// caller's table.
        /// </summary>
        public CompanyProfiles(ConnectedUser aConnectedUser, ref Drabezo.TorveNo.DataLayer.DLGeneral.STCOMPANYPROFILEDataTable aData)
            : base(aConnectedUser)
        {
            _data = aData;
            ResetList();
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            return _data;
        }

        public override bool Contains(int aId)
        {
            return _data.FindBycompany_id(aId) != null;
        }

        public override void Refresh()
        {
            _data = new Drabezo.TorveNo.DataLayer.DLGeneral.STCOMPANYPROFILEDataTable();

            using (STCOMPANYPROFILETableAdapter ta = new STCOMPANYPROFILETableAdapter(ConnectedUser.ConnectionString))
            {
                ta.Fill(_data);
                ResetList();
            }
        }

        /// <summary>
        /// Resets the list of companies to reflect the existing rows in the data table
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (Drabezo.TorveNo.DataLayer.DLGeneral.STCOMPANYPROFILERow oItem in _data.Rows)
                {
                    // Rows marked deleted stay in the table until Update sends them, so they are
                    // skipped here to keep Items in step with what the user sees.
                    if (oItem.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new CompanyProfile(ConnectedUser, oItem));
                    }
                }
            }
        }

        public override CompanyProfile AddNew()
        {
            var oNewRow = _data.NewSTCOMPANYPROFILERow();
            oNewRow.company_name = string.Empty;
            oNewRow.sepa_prefix = string.Empty;
            oNewRow.address = string.Empty;
            oNewRow.city = string.Empty;
            oNewRow.zip = string.Empty;
            // The country defaults to that of the first active club of the user.
            oNewRow.country = ConnectedUser.Clubs.GetFirstActiveClub.CountryCode;
            oNewRow.vat_number = string.Empty;
            oNewRow.responsible_fullname = string.Empty;

            _data.Rows.Add(oNewRow);
            ResetList();

            // IsNew is set only on the returned wrapper; the ones rebuilt by ResetList do not
            // carry it.
            return new CompanyProfile(ConnectedUser, oNewRow) { IsNew = true };
        }

        public override bool Delete(int id)
        {
            // A profile still referenced by any club of the connected user is kept and false is
            // returned; the caller must not assume the row is gone.
            foreach (Club c in ConnectedUser.Clubs)
            {
                if (c.CompanyProfile?.Id == id)
                {
                    return false; //no deletion, this is still used by a club
                }
            }

            // An unknown id is ignored and still reports true. Delete only marks the row, so the
            // removal reaches the database on the next Update.
            _data.FindBycompany_id(id)?.Delete();
            ResetList();

            return true;
        }

        public override void Update()
        {
            using (STCOMPANYPROFILETableAdapter ta =
                new STCOMPANYPROFILETableAdapter(ConnectedUser.ConnectionString))
            {
                // Sends pending inserts, edits and deletes, after which the list is rebuilt from
                // the table.
                ta.Update(_data);
                ResetList();
            }
        }

        /// <summary>
        /// lookup by id
        /// only by id, since dropdownlist will provide this id's
        /// </summary>
        public CompanyProfile FindByCompanyId(int id)
        {
            DataLayer.DLGeneral.STCOMPANYPROFILERow rw = _data.FindBycompany_id(id);

            // A miss triggers a reload only when there are no pending local changes, since Refresh
            // replaces the table and would drop unsaved edits, and at most once per
            // MissRefreshInterval so repeated lookups of an unknown id do not hit the database
            // each time.
            if (rw == null && _data.GetChanges() == null && DateTime.UtcNow - _lastMissRefresh > MissRefreshInterval)
            {
                _lastMissRefresh = DateTime.UtcNow;
                Refresh();
                rw = _data.FindBycompany_id(id);
            }

            return rw != null ? new CompanyProfile(ConnectedUser, rw) : null;
        }

        /// <summary>
        /// Time of last refresh executed to find a non existing item
        /// </summary>
        private DateTime _lastMissRefresh = DateTime.MinValue;
        /// <summary>
        /// Minimum period between refreshes executed to find a non existing item
        /// </summary>
        private static readonly TimeSpan MissRefreshInterval = TimeSpan.FromSeconds(10);
    }
}
