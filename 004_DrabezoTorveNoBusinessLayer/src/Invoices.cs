using System;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a collection of invoices for a member.
    /// </summary>
    public class Invoices : BaseEnumerable<Invoice>
    {
        #region == Fields ==

        /// <summary>
        /// Contains the underlying data.
        /// </summary>
        private STINVOICEDataTable mInvoices;

        /// <summary>
        /// Contains de member id.
        /// </summary>
        private readonly int mMemberId;

        /// <summary>
        /// Contains the relation id. The relation (GIM / Sportlink) of the member.
        /// </summary>
        private readonly int mRelationId;

        /// <summary>
        /// Contains the start date for the invoices.
        /// </summary>
        private readonly DateTime mFrom;

        /// <summary>
        /// Contains the end date for the invoices.
        /// </summary>
        private readonly DateTime mTo;

        /// <summary>
        /// Contains flag that states whether invoices should include from the child members or not.
        /// </summary>
        private readonly bool mIncludeChildMembers;
        #endregion

        #region == Methods ==

        /// <summary>
        /// Looks only at invoices loaded by the last Refresh.
        /// </summary>
        public bool Contains(int aId)
            {
            return mInvoices.FindByinvoice_id(aId) != null;
        }
        #endregion
        #region == Constructor ==

        /// <summary>
        /// Constructs a object from the database.
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aRelationId"></param>
        /// <param name="aMemberId"></param>
        /// <param name="aFrom"></param>
        /// <param name="aTo"></param>
        /// <param name="aIncludeChildMembers"></param>
        public Invoices(ConnectedUser aConnectedUser, int aRelationId, int aMemberId, DateTime aFrom, DateTime aTo, bool aIncludeChildMembers = false) : base(aConnectedUser)
        {
            mMemberId = aMemberId;
            mRelationId = aRelationId;
            mFrom = aFrom;
            mTo = aTo;
            mIncludeChildMembers = aIncludeChildMembers;

            // Loads immediately, so building the collection always queries the database.
            Refresh();
        }
        #endregion

        #region == Implementation IBusinessObject ==

        public Invoice FindById(int aId)
        {
            if (Contains(aId))
            {
                return new Invoice(ConnectedUser, mInvoices.FindByinvoice_id(aId));
            }
            else
            {
                return null;
            }
        }

        public void Refresh()
        {
            using (var ada = TableAdapters.InvoiceTableAdapter)
            {
                if (mIncludeChildMembers)
                {
                    // The child-member query also returns invoices of members linked as children
                    // of this member.
                    mInvoices = ada.GetDataByMemberIdAndChilds(mRelationId, mMemberId, mFrom, mTo);
                }
                else
                {
                    mInvoices = ada.GetDataByMemberId(mRelationId, mMemberId, mFrom, mTo);
                }
                
                ResetList();
            }
        }
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();

				foreach (DataRow row in mInvoices.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        // Wraps each loaded row; Invoice objects share the rows of this table.
                        Items.Add(new Invoice(ConnectedUser, (STINVOICERow)row));
                    }
                }
            }
        }
        #endregion
    }        
}
