/*
 * Returns the most recent logged-on time in member history, or null when the query gives none; the
 * adapter comes from the connected user and is disposed after the one query.
 */
using System;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using static Drabezo.TorveNo.DataLayer.DLMember;


namespace Drabezo.TorveNo.BusinessLayer
{
    public static class ClientStartupChecks
    {
        public static DateTime? LastMemberHistoryLoggedOn(ConnectedUser aConnectedUser)
        {
            using (STMEMBERHISTORYTableAdapter adapter = aConnectedUser.TableAdapters.MemberHistoryTableAdapter)
            {
                return (DateTime?)adapter.SelectLastLoggedOn();
            }
        }
    }
}
