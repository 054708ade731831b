/*
 * Loads the STSETOPTION rows for one set id once, when constructed, and GetData hands out that
 * same table; nothing here reloads or saves it.
 */
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActivityOptions : BusinessObject
    {
        private readonly STSETOPTIONDataTable _data;

        public STSETOPTIONDataTable GetData() {
            return _data;
        }

        public ActivityOptions(ConnectedUser aConnectedUser, string aSetId)
        {
            ConnectedUser = aConnectedUser;
            using (STSETOPTIONTableAdapter lAdapter = TableAdapters.SetoptionTableAdapter)
                _data = lAdapter.GetDataById(aSetId);
        }
    }
}
