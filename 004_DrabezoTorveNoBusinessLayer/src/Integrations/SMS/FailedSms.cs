/*
 * Files an SMS that could not be sent as an outbox row for the given owner. The row carries the
 * member id found from the number, or 0, and the reason cut to 250 characters. Clients are then
 * signalled about the outbox.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.SMS
{
   /// <summary>
   /// Files an SMS that could not be sent in the outbox, together with the reason.
   /// </summary>
   public static class FailedSms
   {
      public const string ClientPc = "genapi";

      public static void File(ConnectedUser aConnectedUser, int aOwnerId, string aNumber, string aMessage, string aReason)
      {
         var lReasonText = aReason ?? "";
         var lMemberId = 0;

         // Any exception from the number conversion or the member lookup is swallowed, so the row
         // is still inserted with member id 0.
         try
         {
            using (var lMember = new Member(aConnectedUser, SpryngFactory.ToPlusFormat(aNumber), IdType.Mobile, true, null))
            {
               lMemberId = lMember.Id;
            }
         }
         catch
         {}

         // A 260-character reason keeps its first 250 characters. A null reason is stored as an
         // empty string.
         if (lReasonText.Length > 250) lReasonText = lReasonText.Substring(0, 250);

         using (var lOutBox = aConnectedUser.TableAdapters.OutBoxTableAdapter)
         {
            lOutBox.Insert(0, "", aMessage ?? "", (aNumber ?? "").Trim(), DateTime.Now, "", ClientPc, false, lMemberId, lReasonText, aOwnerId,
                           null, "", true, null, null, false, null, null, null, null, "", "", null, null, null, null, "");
            aConnectedUser.SignalClients("OUTBOX", 0, null, "", "");
         }
      }
   }
}
