using System.Linq;
using System.Windows;

namespace TorveNo
{
    // ================================================================
    //  Invoicing a confirmation - the part that belongs to the sales
    //  module, shared by the overview and the detail.
    // ================================================================
    //  A club can invoice under more than one name, so when there is a
    //  choice to make it is asked first. A single one (or none) invoices
    //  straight away. Returns whether to go ahead, and which invoice
    //  relation to use.
    internal static class SalesOrderInvoicing
    {
        /// <summary>
        /// Only active relations the current employee may use for the current club are offered;
        /// with no current club, club id 0 is checked.
        /// </summary>
        public static (bool Proceed, Drabezo.TorveNo.BusinessLayer.InvoiceRelation Relation) PickRelation(Window aOwner, Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser)
        {
            var lRelations = new System.Collections.Generic.List<Drabezo.TorveNo.BusinessLayer.InvoiceRelation>();
            try
            {
                int lClubId = aUser.CurrentClub?.Id ?? 0;
                foreach (Drabezo.TorveNo.BusinessLayer.InvoiceRelation lRel in aUser.InvoiceRelations)
                    if (lRel.Active && lRel.HasClubAccess(lClubId, aUser.CurrentEmployee)) lRelations.Add(lRel);
            }
            catch (System.Exception ex) { DebugLog.Warn("factuurdossiers: " + ex.Message, "Pos"); }

            // None or one relation needs no choice; a null relation still means proceed.
            if (lRelations.Count == 0) return (true, null);
            if (lRelations.Count == 1) return (true, lRelations[0]);

            int lIdx = CommandLinkWindow.Ask(aOwner, T.Get("lblInvoicerelation"),
                string.Empty, null, lRelations.Select(r => r.Description).ToArray());
            // A negative index means the choice was dismissed, so invoicing is cancelled.
            if (lIdx < 0) return (false, null);
            return (true, lRelations[lIdx]);
        }
    }
}
