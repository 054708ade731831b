using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System.Drawing.Imaging;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a Invoice payment in the database.
    /// </summary>
    public class InvoicePayment : BusinessObject
    {
        #region == Fields ==

        /// <summary>
        /// Contains the underlying payment data.
        /// </summary>
        private readonly STINVOICEPAYMENTRow mData;

        #endregion

        #region == Properties ==

        /// <summary>
        /// Gets the payment id
        /// </summary>
        public int Id
        {
            // Wraps the row without copying it, so setters change that row and need a separate
            // table-adapter update to persist.
            get { return mData.payment_id; }
        }

        /// <summary>
        /// A null created_by becomes an empty string instead of throwing from the typed row.
        /// </summary>
        public string CreatedBy => !mData.Iscreated_byNull() ? mData.created_by : string.Empty;

        public DateTime CreatedOn => mData.created_on;

        public int PayMethodId
        {
            get { return mData.pay_id; }
        }

        /// <summary>
        /// Contructor for a IncoicePayment object.
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aData"></param>
        public InvoicePayment(ConnectedUser aConnectedUser, STINVOICEPAYMENTRow aData)
        {
            // Stores the row as given; nothing here writes it to the database.
            ConnectedUser = aConnectedUser;
            mData = aData;
        }
        /// <summary>
        /// Retrieve the payment amount,
        /// </summary>
        public decimal Amount
        {
            get { return mData.amount; }
            set { mData.amount = value; }
        }

        public string Note
        {
            get { return mData.note; }
            set { mData.note = value; }
        }
        #endregion
    }
}
