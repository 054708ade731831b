/*
 * Creates a payment method in two steps: one table-adapter Insert writes the row, then a separate
 * connection reads the last id and, when a picture is given, stores a resized PNG copy and its
 * hash under that id. The new id is not passed to Insert, so the picture is attached to whatever
 * id DLPayMethods.SelectLastId reports after the insert.
 */
using Drabezo.TorveNo.DataLayer; 
using System; 
using System.Drawing.Imaging; 

namespace Drabezo.TorveNo.BusinessLayer; 

public class PayMethodFactory : BusinessObject
{
    public PayMethodFactory(ConnectedUser aConnectedUser)
    {
        ConnectedUser = aConnectedUser;
    }

    public void Add(string aDescription, bool aShowInBar, bool aCheckRemainder, bool aIsRevenue, bool aOpenDrawer, bool aPrintTicket, 
        bool aShowInMembersub, bool aCheckRemainderFuture, bool aSendTerminal, bool aShowNote, bool aIsCoupon, int? aSeqNo = null, bool aAutoPayment = false, 
        bool aAskReceived = false, byte[] aPicture = null, bool aImmediate = false)
    {
        using (DataLayer.DLGeneralTableAdapters.STPAYTableAdapter oTa = TableAdapters.PayTableAdapter)
        {
            oTa.Insert(aDescription, aImmediate, aShowInBar, false, aCheckRemainder, aIsRevenue, aOpenDrawer, aPrintTicket, aShowInMembersub, 
                aCheckRemainderFuture, false, aSendTerminal, aShowNote, aIsCoupon, 0, aSeqNo, 
                aAutoPayment, (string)null, aAskReceived);
            using (var vSqlConnection = ConnectedUser.GetConnection())
            {
                int? vPayId = DLPayMethods.SelectLastId(vSqlConnection);
                if (aPicture != null)
                {
                    // Width and height are both bounded by PayMethod.ImageMaxSize, and the hash is
                    // taken from the resized bytes, not the original ones.
                    byte[] vResizedPic = ClubUtilities.ResizeImage(aPicture, PayMethod.ImageMaxSize, PayMethod.ImageMaxSize, ImageFormat.Png);
                    string vNewHashKey = ClubUtilities.Hash(vResizedPic);
                    DLPayMethods.UpdatePicture(vSqlConnection, vResizedPic, vNewHashKey, Convert.ToInt32(vPayId));
                }
            }
        }
    }
}
