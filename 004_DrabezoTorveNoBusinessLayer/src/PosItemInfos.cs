/*
 * Holds the extra-info lines of one POS item, filtered from the user-wide PosItemInfos table, and
 * changes those lines in the database. After each change it writes through the data layer, sets
 * ConnectedUser.PosItemInfos to null and then rebuilds the local list from that property. It also
 * supplies the translated title and subtitle for the screen.
 */
using Drabezo.TorveNo.DataLayer;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItemInfos : BusinessObject
    {
        #region Constructor & destructor
        public PosItemInfos(ConnectedUser aConnectedUser, int aItemId)
        {
            ConnectedUser = aConnectedUser;
            mId = aItemId;
            ResetList();
        }
        #endregion

        #region Fields
        private readonly int mId;
        private List<PosItemInfo> mInfos;
        #endregion
        
        #region Screen Text
        public string ScreenTitle(string aLanguageId = null)
        {
            return ScreenText("lblExtraInfo", aLanguageId);
        }

        public string ScreenSubtitle(string aLanguageId = null)
        {
            return ScreenText("msgAddExtraInformationAboutThisArticl", aLanguageId);
        }

        private string ScreenText(string aKey, string aLanguageId)
        {
            var myTxt = aLanguageId == null ? Translate(aKey) : Translate(aKey, aLanguageId);
            // Ampersands are removed, so "E&xtra info" becomes "Extra info". A null translation
            // yields an empty string.
            return myTxt?.Replace("&", string.Empty) ?? string.Empty;
        }
        #endregion

        #region Properties
        public List<PosItemInfo> Infos
        {
            get
            {
                return mInfos;
            }
        }
        #endregion

        #region Methods
        private void ResetList()
        {
            mInfos = new List<PosItemInfo>();
            // Scans the whole shared table and keeps only the rows of this item, in table order.
            // The rows are not sorted by sequence number.
            foreach (DLPos.STPOSITEMINFORow myRow in ConnectedUser.PosItemInfos)
            {
                if (myRow.item_id != mId)
                {
                    continue;
                }
                mInfos.Add(new PosItemInfo(myRow));
            }
        }

        public void DeleteAllInfos()
        {
            using (var myConnection = ConnectedUser.GetConnection())
            {
                DLPosItemInfos.DeleteByPosItemId(myConnection, mId);
            }
            ConnectedUser.PosItemInfos = null;
            ResetList();
        }

        public void Add(int aSequenceNo, string aText, decimal aExtraAmount)
        {
            // Text longer than 50 characters is cut to its first 50 without notice. A null text
            // throws here.
            if (aText.Length > 50)
            {
                aText = aText.Substring(0, 50);
            }
            using (var myAdapter = TableAdapters.PosItemInfoTableAdapter)
            {
                myAdapter.Insert(mId, aSequenceNo, aText, aExtraAmount);
                ConnectedUser.PosItemInfos = null;
                ResetList();
            }
        }

        public void Delete(int aSequenceNo)
        {
            using (var myConnection = ConnectedUser.GetConnection())
            {
                DLPosItemInfos.DeleteInfo(myConnection, mId, aSequenceNo);
            }
            ConnectedUser.PosItemInfos = null;
            ResetList();
        }
        #endregion
    }
}
