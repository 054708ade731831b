/*
 * Read-only snapshot of one extra-info line of a POS item. Its values are copied from a data row
 * when it is built, so later changes to that row do not show here.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItemInfo : BusinessObject
    {
        #region Constructors
        public PosItemInfo(DLPos.STPOSITEMINFORow aRow)
        {
            mInfoText = aRow.info_text;
            mExtraAmount = aRow.extra_amount;
            mSequenceNo = aRow.sequence_no;
        }
        #endregion

        #region Fields
        private readonly string mInfoText;
        private readonly decimal mExtraAmount;
        private readonly int mSequenceNo;
        #endregion

        #region Properties
        public string InfoText
        {
            get
            {
                return mInfoText;
            }
        }

        public decimal ExtraAmount
        {
            get
            {
                // Rounding happens on every read, not when the value is stored. Math.Round rounds
                // half to even by default, so 2.345 is returned as 2.34.
                return Math.Round(mExtraAmount, 2);
            }
        }

        public int SequenceNo
        {
            get
            {
                return mSequenceNo;
            }
        }
        #endregion
    }
}
