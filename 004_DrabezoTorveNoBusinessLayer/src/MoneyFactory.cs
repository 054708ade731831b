/*
 * Records cash added at a POS point: an employee without bar tender rights gets the no-access
 * result, otherwise one money row is inserted with the current time, the employee's full name, the
 * note and the club id.
 */
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer {
    public class MoneyFactory : BusinessObject {
        public MoneyFactory(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        public ReturnModel AddMoney(decimal aAmount, Employee aEmployee, Club aClub, int aPosPointId, string aNote) {
            if (!aEmployee.AllowBarTender) {
                return ReturnModelNoAccessEmployee;
            }
            using (var TA = TableAdapters.PosMoneyTableAdapter) {
                TA.Insert(aAmount, aPosPointId, Now, aEmployee.FullName, aNote, aClub.Id, null);
                return new ReturnModel();
            }
        }
    }
}
