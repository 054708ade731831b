/*
 * Holds the sub items linked to one item as a list of item objects and changes those links in the
 * database. ResetList builds the list from the rows in ConnectedUser.PosItemSubItems. Each change
 * method writes through DLPosItemSubItems on its own connection, sets that shared property to null
 * and then rebuilds the list, so SubItems follows what the property yields after the change.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItemSubItems : BusinessObject
    {
        private readonly int mId;
        /// <summary>
        /// Replaced, not edited, on every ResetList, so a list taken from SubItems earlier keeps
        /// its old contents.
        /// </summary>
        private List<PosItem> mSubItems;

        /// <summary>Page heading.</summary>
        public string ScreenTitle(string aLanguageId = null)
        {
            return ScreenText("lblSubItems", aLanguageId);
        }

        /// <summary>Intro text for the page.</summary>
        public string ScreenSubtitle(string aLanguageId = null)
        {
            return ScreenText("msgAddSubArticlesToThisArticle", aLanguageId);
        }

        private string ScreenText(string aKey, string aLanguageId)
        {
            // Some translations contain accelerator signs (Dutch uses '&'), these are not shown on the page
            string lRaw = aLanguageId == null ? this.Translate(aKey) : this.Translate(aKey, aLanguageId);
            return (lRaw == null ? null : lRaw.Replace("&", string.Empty)) ?? string.Empty;
        }

        public List<PosItem> SubItems
        {
            get { return mSubItems; }
        }

        public PosItemSubItems(ConnectedUser aConnectedUser, int aItemId)
        {
            this.ConnectedUser = aConnectedUser;
            mId = aItemId;
            ResetList();
        }

        /// <summary>
        /// Link rows whose sub item id is not found in PosItems are skipped.
        /// </summary>
        private void ResetList()
        {
            mSubItems = new List<PosItem>();
            foreach (STPOSITEMSUBITEMRow lRow in this.ConnectedUser.PosItemSubItems)
            {
                if (lRow.item_id == mId)
                {
                    PosItem lItem = this.ConnectedUser.PosItems.FindById(lRow.sub_item_id);
                    if (lItem != null)
                    {
                        // A new object is built from the found item's row, so the link's AltCost
                        // set next lands on this object and not on the one PosItems returned.
                        PosItem lSubItem = new PosItem(this.ConnectedUser, lItem._row);
                        // AltCost is only set when the link row has a cost; otherwise the new item
                        // keeps its starting value.
                        if (!lRow.IscostNull())
                        {
                            lSubItem.AltCost = lRow.cost;
                        }
                        mSubItems.Add(lSubItem);
                    }
                }
            }
        }

        public void DeleteAllSubItems()
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DLPosItemSubItems.DeleteByPosItemId(lConnection, mId);
            }
            this.ConnectedUser.PosItemSubItems = null;
            ResetList();
        }

        public void DeleteAllLinkedSubItems()
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DLPosItemSubItems.DeleteAllLinkedPosItems(lConnection, mId);
            }
            this.ConnectedUser.PosItemSubItems = null;
            ResetList();
        }

        /// <summary>
        /// aAltCost may be null and is handed to the data layer as it is, together with the
        /// sequence number.
        /// </summary>
        public void Add(Int32 aSequenceNo, Int32 aSubItemId, decimal? aAltCost)
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DLPosItemSubItems.InsertItem(lConnection, mId, aSubItemId, aSequenceNo, aAltCost);
            }
            this.ConnectedUser.PosItemSubItems = null;
            ResetList();
        }

        public void Delete(Int32 aSubItemId)
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DLPosItemSubItems.DeleteSubItem(lConnection, mId, aSubItemId);
            }
            this.ConnectedUser.PosItemSubItems = null;
            ResetList();
        }
    }
}
