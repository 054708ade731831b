/*
 * Loads the mail overview for one member, optionally narrowed by a sale id, and exposes it as a
 * list of CommunicationItem objects sorted newest first. The constructor stores MemberId and
 * SaleId and calls Refresh at once, so the list is already filled when the object is created.
 * Refresh can be called again after those public fields change. Refresh replaces the backing table
 * and rebuilds Items under the base class Lock, and GetListCommunicationItem copies Items under
 * the same lock, so a copy is not taken while the list is being rebuilt.
 */
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public class Communication : BaseEnumerable<Communication.CommunicationItem>
    {
        /// <summary>
        /// A new table replaces this one on every Refresh. Getdata returns the table from the last
        /// Refresh, including the rewritten mtype column.
        /// </summary>
        private STMAILOVERVIEWDataTable mData;
        public int MemberId;
        public int SaleId;

        public STMAILOVERVIEWDataTable Getdata
        {
            get { return mData; }
        }

        /// <summary>
        /// aSaleId defaults to -1 and is passed unchanged to FillByMemberId, so the query decides
        /// what that value selects.
        /// </summary>
        public Communication(ConnectedUser aConnectedUser, int aMemberId, int aSaleId = -1)
        : base(aConnectedUser)
        {
            MemberId = aMemberId;
            SaleId = aSaleId;

            Refresh();
        }

        public void Refresh()
        {
            mData = new STMAILOVERVIEWDataTable();
            using (var lTableAdapter = TableAdapters.MAILOVERVIEWTableAdapter)
            {
                // The table is filled before the lock is taken, so the database call does not
                // block readers of Items.
                lTableAdapter.FillByMemberId(mData, MemberId, SaleId);

                lock (Lock)
                {
                    Items.Clear();
                    // An empty filter keeps every row, and the sort string orders them by sent_on
                    // descending, so Items ends up newest first.
                    foreach (STMAILOVERVIEWRow lReader in mData.Select("", mData.sent_onColumn.ColumnName + " desc"))
                    {
                        if (lReader.RowState == DataRowState.Deleted) continue;

                        // A null mtype is treated as an empty string. Only "1", "2" and "3" map to
                        // MailBoxType 1, 2 and 3. Any other value gives 0 and leaves ItemType
                        // null.
                        var lMailBoxType = lReader.IsmtypeNull() ? string.Empty : lReader.mtype;
                        var lItem = new CommunicationItem
                        {
                            ItemDate = lReader.sent_on,
                            Subject = lReader.IsmessageNull() ? "" : lReader.message,
                            Address = lReader.Isrecipient_addressNull() ? "" : lReader.recipient_address,
                            ItemTypeNumber = lReader.IsitypeNull() ? 0 : lReader.itype,
                            ReadOn = lReader.Isread_onNull() ? null : (DateTime?)lReader.read_on,
                            MailBoxType = lMailBoxType == "1" ? 1 : (lMailBoxType == "2" ? 2 : (lMailBoxType == "3" ? 3 : 0))
                        };
                        // The same code also picks a translated label for ItemType.
                        if (lMailBoxType == "1")
                        {
                            lItem.ItemType = Translate("LBLSENTITEMS");
                        }
                        else if (lMailBoxType == "2")
                        {
                            lItem.ItemType = Translate("lblInBox");
                        }
                        else if (lMailBoxType == "3")
                        {
                            lItem.ItemType = Translate("lbloutBox");
                        }
                        // Writes the translated label back into the row's mtype column in place of
                        // the code, and an unknown code becomes an empty string. Callers of
                        // Getdata therefore see labels, not codes.
                        lReader.mtype = lItem.ItemType ?? string.Empty;
                        lItem.ItemDate = lReader.sent_on;
                        lItem.MessageId = lReader.id;
                        Items.Add(lItem);
                    }
                }
            }
        }

        public List<CommunicationItem> GetListCommunicationItem()
        {
            lock (Lock)
            {
                return Items.ToList();
            }
        }

        /// <summary>
        /// Holds the data for one overview row. Null database values arrive as empty strings, 0 or
        /// a null ReadOn.
        /// </summary>
        public class CommunicationItem : BusinessObject
        {
            public DateTime ItemDate;
            public string Subject;
            public string Address;
            public string ItemType;
            public int MailBoxType;
            public int ItemTypeNumber;
            public int MessageId;
            public DateTime? ReadOn;
        }

    }
}
