using System;
using System.Collections.Generic;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CodaboxInterfaces : BaseEnumerable<CodaboxInterface>
    {
        private STCODABOXDataTable _data;

        public CodaboxInterfaces(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            try
            {
                _data = new STCODABOXDataTable();
                using (var lAdapter = TableAdapters.CODABOXTableAdapter)
                {
                    lAdapter.Fill(_data);
                    BuildList();
                }
            }
            catch
            {
                throw;
            }
        }


        public STCODABOXDataTable GetData => _data;


        private void BuildList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STCODABOXRow lRow in _data)
                {
                    Items.Add(new CodaboxInterface(ConnectedUser, lRow));
                }
            }
        }


        public void Delete(int aId)
        {
            // The row is removed from the in-memory table and accepted before the database delete.
            // FindByinterface_id returns null for an unknown id, and the Delete call on it then
            // throws.
            _data.FindByinterface_id(aId).Delete();
            _data.AcceptChanges();
            using (var lAdapter = TableAdapters.CODABOXTableAdapter)
            {
                lAdapter.Delete(aId);
                // The list is rebuilt from _data, so callers holding old CodaboxInterface objects
                // may still see the deleted row.
                BuildList();
            }
        }


        /// <summary>
        /// The name is cut to 50 characters before the insert. The table is then refilled so the
        /// new row, with its database-assigned id, appears in the list.
        /// </summary>
        public void Add(string aName, string aFeedId, string aUserId, string aPassword, string aRecipients, DateTime? aLastRunTimeStamp, int aType, int ownerId)
        {
            aName = BusinessObject.Truncate(aName, 50);
            using (var lAdapter = TableAdapters.CODABOXTableAdapter)
            {
                lAdapter.Insert(aName, aFeedId, aUserId, aPassword, aRecipients, aLastRunTimeStamp, aType, ownerId, null);
                var dt = new STCODABOXDataTable();
                lAdapter.Fill(dt);
                _data = dt;
                BuildList();
            }
        }


        // Provide interface credentials for a given club. Club-specific credentials win; otherwise
        // fall back to credentials that live in the shared account (owner_id = 0).
        public CodaboxInterface FindCredentialsForClub(int aClubId)
        {
            List<CodaboxInterface> lCandidates = GetCredentialCandidatesForClub(aClubId);
            return lCandidates.Count > 0 ? lCandidates[0] : null;
        }


        // All credential-bearing, non-disabled interfaces in order of preference for the given club:
        // club's own credentials first, then the shared account (owner_id = 0), then the given sibling
        // clubs. Within each group the most recently run interface comes first.
        public List<CodaboxInterface> GetCredentialCandidatesForClub(int aClubId, ICollection<int> aSiblingClubIds = null)
        {
            var lOwn = new List<CodaboxInterface>();
            var lShared = new List<CodaboxInterface>();
            var lSibling = new List<CodaboxInterface>();

            foreach (CodaboxInterface lIface in this)
            {
                if (!lIface.HasCredentials || lIface.IsDisabled) continue;
                if (lIface.OwnerId == aClubId)
                {
                    lOwn.Add(lIface);
                }
                else if (lIface.OwnerId == 0)
                {
                    lShared.Add(lIface);
                }
                else if (aSiblingClubIds != null && aSiblingClubIds.Contains(lIface.OwnerId))
                {
                    lSibling.Add(lIface);
                }
            }

            // Newest-first within the club's own credentials, shared account, and sibling clubs.
            SortByLastRun(lOwn);
            SortByLastRun(lShared);
            SortByLastRun(lSibling);

            // lOwn is reused as the result list rather than copied, so the order is own, then
            // shared, then sibling.
            var lCandidates = lOwn;
            lCandidates.AddRange(lShared);
            lCandidates.AddRange(lSibling);
            return lCandidates;
        }


        private static void SortByLastRun(List<CodaboxInterface> aInterfaces)
        {
            // The arguments are swapped to give a descending sort. An interface with no timestamp
            // counts as DateTime.MinValue and sorts last in its group.
            aInterfaces.Sort((aLeft, aRight) => LastRun(aRight).CompareTo(LastRun(aLeft)));
        }


        private static DateTime LastRun(CodaboxInterface aInterface)
        {
            return aInterface.HasLastRunTimestamp ? aInterface.LastRunTimestamp : DateTime.MinValue;
        }


        // Interfaces configured for a specific Codabox user (login). Only interfaces whose UserId
        // matches are returned; it is empty when the user has no interface yet.
        public List<CodaboxInterface> FindByUser(string aUserId)
        {
            var lResult = new List<CodaboxInterface>();
            foreach (CodaboxInterface lIface in this)
            {
                if (lIface.HasUserId && IsSameUser(lIface.UserId, aUserId)) lResult.Add(lIface);
            }
            return lResult;
        }


        // Store a single webservice password on every interface that shares the same user.
        // aExceptInterfaceId is skipped. Returns how many rows were updated.
        public int SyncPasswordForUser(string aUserId, string aPassword, int aExceptInterfaceId = 0)
        {
            int lUpdated = 0;
            foreach (CodaboxInterface lIface in FindByUser(aUserId))
            {
                if (lIface.Id == aExceptInterfaceId) continue;
                if (lIface.HasPassword && lIface.Password == aPassword) continue;
                lIface.Password = aPassword;
                lIface.Update();
                lUpdated++;
            }
            return lUpdated;
        }


        private static bool IsSameUser(string aUserId, string aOtherUserId)
        {
            return string.Equals((aUserId ?? string.Empty).Trim(), (aOtherUserId ?? string.Empty).Trim(),
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
