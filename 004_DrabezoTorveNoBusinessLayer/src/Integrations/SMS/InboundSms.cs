/*
 * Files an inbound SMS or WhatsApp message in the club inbox and then hands it to the assistant.
 * The sender's number is matched first as a member, then as an employee, then as a prospect, and
 * the match gives the sender's name and ids. Deliver also takes the owning club from that match.
 * DeliverForClub keeps the owner it is given. Both pass the same owner to the inbox, to
 * AgentRouter and, for WhatsApp only, to LeadBotWhatsApp, in that order.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.SMS
{
   /// <summary>
   /// Delivery of a chat message received over SMS or WhatsApp into the
   /// club inbox and the club assistant.
   /// </summary>
   public static class InboundSms
   {
      public const string WhatsAppSubject = "WhatsApp";

      /// <summary>
      /// Subject under which the inbound message is filed. Empty for SMS,
      /// "WhatsApp" for the WhatsApp channel so the inbox can tell the two apart.
      /// </summary>
      private static string InboxSubjectFor(AgentChannel aChannel)
      {
         return aChannel == AgentChannel.WhatsApp ? WhatsAppSubject : "";
      }

      /// <summary>
      /// Delivers an inbound message for the club owning the sender
      /// (member > employee > prospect).
      /// </summary>
      public static void Deliver(ConnectedUser aConnectedUser, string aFrom, string aMessage, AgentChannel aChannel = AgentChannel.Sms)
      {
         var lMemberName = "";
         int? lMemberId = null;
         int? lEmpId = null;
         int? lProspectId = null;
         // Owner 0 means no club is known yet. If it stays 0 the message is still filed and routed
         // with owner 0.
         var lOwnerId = 0;

         // With exactly one active club, that club is the default owner. A matched member,
         // employee or prospect overrides it.
         if (aConnectedUser.Clubs.ActiveCount == 1)
         {
            lOwnerId = aConnectedUser.Clubs.GetFirstActiveClub.Id;
         }

         try
         {
            // A member is looked up by mobile number. The employee and prospect lookups run only
            // when this lookup throws, so a member match takes priority.
            using (var lMember = new Member(aConnectedUser, aFrom, IdType.Mobile, true, null))
            {
               lMemberName = lMember.FullName;
               lOwnerId = lMember.OwnerId;
               lMemberId = lMember.Id;
            }
         }
         catch
         {
            var lId = aFrom ?? "";
            if (lId.Length > 9)
            {
               // Numbers longer than 9 characters lose their international prefix and get a
               // leading percent sign. For example, "0032470123456" drops four characters and
               // "+32470123456" drops three, and both become "%470123456". Numbers of 9 characters
               // or fewer are passed unchanged.
               lId = lId.StartsWith("00") ? ("%" + lId.Substring(4)) : ("%" + lId.Substring(3));
            }
            var lEmpId2 = aConnectedUser.WithConnection(cn => DataLayer.DLEmployees.GetEmpIdByMobile(cn, lId));

            // An employee id is used only when the search text is longer than 5 characters.
            // Otherwise the prospect lookup runs, even when an employee id was returned.
            if (lEmpId2.HasValue && lId.Length > 5)
            {
               var lEmp = new Employee(aConnectedUser, lEmpId2.Value);
               lMemberName = lEmp.FullName;
               lOwnerId = lEmp.OwnerId;
               lEmpId = lEmp.Id;
            }
            else
            {
               // The prospect search uses the raw sender number, not the trimmed text used for
               // employees.
               lProspectId = aConnectedUser.SaleSaleFactory.SelectIdByMobile(aFrom);
               if (lProspectId.HasValue)
               {
                  var lProspect = new Sales.Sale(aConnectedUser, lProspectId.Value);
                  lMemberName = lProspect.FullName;
                  lOwnerId = lProspect.OwnerId;
               }
            }
         }

         // A WhatsApp message whose sender matched no club is given to the first
         // active club that has WhatsApp configured.
         if (lOwnerId <= 0 && aChannel == AgentChannel.WhatsApp)
         {
            var lWhatsAppClub = aConnectedUser.Clubs
               .Cast<Club>()
               .FirstOrDefault(c => c.Active && aConnectedUser.WhatsAppFactory.IsConfigured(c.Id));
            // If no active club has WhatsApp configured, the owner stays 0.
            lOwnerId = lWhatsAppClub == null ? 0 : lWhatsAppClub.Id;
         }

         // The message is filed before any automated handling, even when no sender or owner was
         // found.
         aConnectedUser.InboxFactory.AddMessage(
            InboxSubjectFor(aChannel), aMessage, aFrom, lOwnerId, lMemberName,
            lMemberId, lEmpId, lProspectId);

         AgentRouter.TryHandle(aConnectedUser, lOwnerId, aChannel, aFrom, aMessage, lMemberId);

         if (aChannel == AgentChannel.WhatsApp)
         {
            LeadBotWhatsApp.TryHandle(aConnectedUser, lOwnerId, aFrom, aMessage, lMemberId, lProspectId);
         }
      }

      /// <summary>
      /// Delivers an inbound message to a specific club (callers that
      /// already know their owner).
      /// </summary>
      public static void DeliverForClub(ConnectedUser aConnectedUser, int aOwnerId, string aFrom, string aMessage, AgentChannel aChannel = AgentChannel.Sms)
      {
         // Unlike Deliver, this method never reads an owner from the matched member, employee or
         // prospect. The caller's aOwnerId is used throughout.
         var lMemberName = "";
         int? lMemberId = null;
         int? lEmpId = null;
         int? lProspectId = null;

         try
         {
            using (var lMember = new Member(aConnectedUser, aFrom, IdType.Mobile, true, null))
            {
               lMemberName = lMember.FullName;
               lMemberId = lMember.Id;
            }
         }
         catch
         {
            var lId = aFrom ?? "";
            if (lId.Length > 9)
            {
               // Same prefix trimming as in Deliver: "0032470123456" becomes "%470123456".
               lId = lId.StartsWith("00") ? ("%" + lId.Substring(4)) : ("%" + lId.Substring(3));
            }
            var lEmpId2 = aConnectedUser.WithConnection(cn => DataLayer.DLEmployees.GetEmpIdByMobile(cn, lId));

            if (lEmpId2.HasValue && lId.Length > 5)
            {
               var lEmp = new Employee(aConnectedUser, lEmpId2.Value);
               lMemberName = lEmp.FullName;
               lEmpId = lEmp.Id;
            }
            else
            {
               lProspectId = aConnectedUser.SaleSaleFactory.SelectIdByMobile(aFrom);
               if (lProspectId.HasValue)
               {
                  var lProspect = new Sales.Sale(aConnectedUser, lProspectId.Value);
                  lMemberName = lProspect.FullName;
               }
            }
         }

         aConnectedUser.InboxFactory.AddMessage(
            InboxSubjectFor(aChannel), aMessage, aFrom, aOwnerId, lMemberName,
            lMemberId, lEmpId, lProspectId);

         AgentRouter.TryHandle(aConnectedUser, aOwnerId, aChannel, aFrom, aMessage, lMemberId);

         if (aChannel == AgentChannel.WhatsApp)
         {
            LeadBotWhatsApp.TryHandle(aConnectedUser, aOwnerId, aFrom, aMessage, lMemberId, lProspectId);
         }
      }
   }
}
